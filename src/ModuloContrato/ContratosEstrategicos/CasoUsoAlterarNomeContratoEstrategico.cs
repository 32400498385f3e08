/*
 * Renames a strategic contract after checking that it exists, that the new name actually differs
 * and that no contract already uses it. The name change is applied to the restored aggregate
 * first. The aggregate is persisted in a unit of work only when every check passes; otherwise a
 * single outcome event, or none, is returned and nothing is saved.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloContrato.ContratosEstrategicos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloContrato.AgregadoContratoEstrategico;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloAtividade;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloContrato;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloPlanejamento;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloContrato.ContratosEstrategicos
{
    internal sealed class CasoUsoAlterarNomeContratoEstrategico : CommandHandler<AlterarNomeContratoEstrategico>
    {
        private readonly RepositorioContratoEstrategico repositorioContratoEstrategico;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeContratoEstrategico(RepositorioContratoEstrategico repositorioContratoEstrategico, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioContratoEstrategico = repositorioContratoEstrategico;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeContratoEstrategico request, CancellationToken cancellationToken)
        {
            var contratoEstrategico = await
                repositorioContratoEstrategico.Restaurar(
                    new IdentidadeContratoEstrategico(
                        new IdentidadePlanejamento(request.IdentidadePlanejamento),
                        new IdentidadeTipoAtividade(request.IdentidadeTipoAtividade)),
                    cancellationToken).NoSync();

            if (contratoEstrategico == null)
            {
                return
                    Resultado.Evento(
                        new ContratoEstrategicoNaoEncontrado(
                            request.IdentidadePlanejamento,
                            request.IdentidadeTipoAtividade));
            }

            // A null NovoNome is handed to AlterarNome as null instead of being wrapped, and it
            // also skips the uniqueness lookup further down.
            var nomeEntidade =
                request.NovoNome == null
                ? null
                : new Solribex.Dominio.Modelo.NomeEntidade(request.NovoNome);

            var eventos = contratoEstrategico.AlterarNome(nomeEntidade);

            // This no-change exit comes before the uniqueness lookup, so when AlterarNome reports
            // NenhumaAlteracaoFoiRealizada, NomeExiste is never consulted.
            if (eventos.ContainsAnyOfType<Solribex.Dominio.Modelo.NenhumaAlteracaoFoiRealizada>()) return Resultado.NenhumEvento;

            if (nomeEntidade != null)
            {
                // A name clash returns before Salvar, so the rename already applied to the
                // in-memory aggregate is dropped and the stored contract keeps its old name.
                if (await repositorioContratoEstrategico.NomeExiste(nomeEntidade, cancellationToken).NoSync()) return
                        Resultado
                            .Evento(
                                new NomeContratoEstrategicoJaExiste(nomeEntidade.Valor));
            }

            using (var unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                // Commit is reached only when Salvar completes without throwing.
                await repositorioContratoEstrategico.Salvar(contratoEstrategico, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The event reports the raw NovoNome from the request, which may be null.
            return
                Resultado
                .Evento(
                    new NomeContratoEstrategicoAlterado(
                        request.IdentidadePlanejamento,
                        request.IdentidadeTipoAtividade,
                        request.NovoNome));
        }
    }
}
