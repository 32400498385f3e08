/*
 * Renames a Talhao while keeping names unique: it restores the aggregate, applies the new name,
 * stops with no event if nothing changed, and stops with NomeTalhaoJaExiste if another record
 * already uses the name. Otherwise the aggregate is saved in a begun-and-committed unit of work
 * and NomeTalhaoAlterado is returned.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloLocal.Talhoes.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloLocal.AgregadoTalhao;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloLocal;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloLocal.Talhoes
{
    internal sealed class CasoUsoAlterarNomeTalhao : CommandHandler<AlterarNomeTalhao>
    {
        private readonly RepositorioTalhao repositorioTalhao;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeTalhao(RepositorioTalhao repositorioTalhao, UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioTalhao = repositorioTalhao;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeTalhao request, CancellationToken cancellationToken)
        {
            Talhao? talhao = await this.repositorioTalhao.Restaurar
            (
                new IdentidadeTalhao(request.Identidade),
                cancellationToken
            ).NoSync();

            if (talhao is null)
                return Resultado.Evento(new TalhaoNaoEncontrado(request.Identidade));

            // Any checks that NomeEntidade applies to the raw NovoNome run here, before the
            // aggregate is touched.
            var nome = new NomeEntidade(request.NovoNome);
            DomainEventCollection eventos = talhao.AlterarNome(nome);

            // The no-change check runs before the uniqueness lookup, so resubmitting the current
            // name returns no event instead of reporting a duplicate of itself.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The aggregate already holds the new name in memory at this point; on a duplicate it
            // is simply never saved.
            bool nomeFoiEncontrado = await this.repositorioTalhao.NomeExiste(nome, cancellationToken).NoSync();
            if (nomeFoiEncontrado)
                return Resultado.Evento(new NomeTalhaoJaExiste(nome.Valor));

            using (var unitOfWork = this.unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();
                await this.repositorioTalhao.Salvar(talhao, unitOfWork.Context).NoSync();
                unitOfWork.Commit();
            }

            return Resultado.Evento(new NomeTalhaoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
