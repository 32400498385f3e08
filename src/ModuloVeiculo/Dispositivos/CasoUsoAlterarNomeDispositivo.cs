/*
 * Renames a device. The handler restores the device, lets the aggregate apply the new name, checks
 * that no device already uses that name, and saves the device in a unit of work. It answers with a
 * single outcome event or with none.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    internal sealed class CasoUsoAlterarNomeDispositivo : CommandHandler<AlterarNomeDispositivo>
    {
        private readonly RepositorioDispositivo repositorioDispositivo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarNomeDispositivo(RepositorioDispositivo repositorioDispositivo,
                                              UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioDispositivo = repositorioDispositivo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarNomeDispositivo request, CancellationToken cancellationToken)
        {
            var dispositivo = await repositorioDispositivo.Restaurar(new IdentidadeDispositivo(request.Identidade), cancellationToken).NoSync();

            if (dispositivo is null)
                return Resultado.Evento(new DispositivoNaoEncontrado(request.Identidade));

            NomeEntidade nomeEntidade = new NomeEntidade(request.NovoNome);

            var eventos = dispositivo.AlterarNome(nomeEntidade);

            // An unchanged name returns no events before the uniqueness check runs, so renaming a
            // device to its current name is not reported as a duplicate.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // The name check runs after the aggregate has changed in memory. If the name is taken,
            // the changed device is dropped without being saved.
            if (await repositorioDispositivo.NomeExiste(nomeEntidade, cancellationToken).NoSync())
                return Resultado.Evento(new NomeDispositivoJaExiste(nomeEntidade.Valor));

            // Saving happens between Begin and Commit inside one unit of work, which is disposed
            // when the block ends.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioDispositivo.Salvar(dispositivo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event repeats the raw name from the request rather than the value held
            // by NomeEntidade.
            return Resultado.Evento(new NomeDispositivoAlterado(request.Identidade, request.NovoNome));
        }
    }
}
