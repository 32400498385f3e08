/*
 * Changes the work front assigned to a device, or clears it. The handler restores the device,
 * checks that the requested work front exists when one is given, asks the device aggregate to
 * apply the change, and saves the device inside a unit of work. Failures come back as returned
 * events rather than exceptions. A change that alters nothing ends the command with no event and
 * no write.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloEmpresa.FrentesTrabalho.Eventos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos;
using Solribex.Capacidade.Aplicacao.Campo.Mensagens.ModuloVeiculo.Dispositivos.Eventos;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloEmpresa.AgregadoFrenteTrabalho;
using Solribex.Capacidade.Dominio.Campo.Modelo.ModuloVeiculo.AgregadoDispositivo;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloEmpresa;
using Solribex.Capacidade.Dominio.Estrutura.Modelo.ModuloVeiculo;
using Solribex.Domain.Application;
using Solribex.Domain.Application.Messaging;
using Solribex.Dominio.Aplicacao;
using Solribex.Dominio.Modelo;

namespace Solribex.Capacidade.Dominio.Campo.CasosDeUso.ModuloVeiculo.Dispositivos
{
    internal sealed class CasoUsoAlterarFrenteTrabalhoDispositivo : CommandHandler<AlterarFrenteTrabalhoDispositivo>
    {
        private readonly RepositorioFrenteTrabalho repositorioFrenteTrabalho;
        private readonly RepositorioDispositivo repositorioDispositivo;
        private readonly UnitOfWorkFactory unitOfWorkFactory;

        public CasoUsoAlterarFrenteTrabalhoDispositivo(RepositorioFrenteTrabalho repositorioFrenteTrabalho,
                                                        RepositorioDispositivo repositorioDispositivo,
                                                        UnitOfWorkFactory unitOfWorkFactory)
        {
            this.repositorioFrenteTrabalho = repositorioFrenteTrabalho;
            this.repositorioDispositivo = repositorioDispositivo;
            this.unitOfWorkFactory = unitOfWorkFactory;
        }

        public async Task<IEnumerable<EventMessage>> Handle(AlterarFrenteTrabalhoDispositivo request, CancellationToken cancellationToken)
        {
            var dispositivo = await repositorioDispositivo.Restaurar(new IdentidadeDispositivo(request.Identidade), cancellationToken).NoSync();

            // An unknown device ends the command before any work-front lookup, and the not-found
            // event carries the requested id.
            if (dispositivo is null)
                return Resultado.Evento(new DispositivoNaoEncontrado(request.Identidade));

            // A request with no value becomes null instead of an identity, and that null is what
            // the aggregate receives.
            IdentidadeFrenteTrabalho frenteTrabalho = request.NovaFrenteTrabalho.HasValue
                                         ? new IdentidadeFrenteTrabalho(request.NovaFrenteTrabalho.Value)
                                         : null;

            // Only a given work front is checked. A missing one stops the command before the
            // device is touched.
            if (frenteTrabalho != null)
            {
                bool frenteTrabalhoExiste = await repositorioFrenteTrabalho.Existe(frenteTrabalho, cancellationToken).NoSync();

                if (!frenteTrabalhoExiste)
                    return Resultado.Evento(new FrenteTrabalhoNaoEncontrada(frenteTrabalho.Valor));
            }

            var eventos = dispositivo.AlterarFrenteTrabalho(frenteTrabalho);

            // If the aggregate's events include the no-change marker, the command returns no
            // events and never opens a unit of work.
            if (eventos.ContainsAnyOfType<NenhumaAlteracaoFoiRealizada>())
                return Resultado.NenhumEvento;

            // Begin must come before the save, and Commit runs before the using block disposes the
            // unit of work.
            using (UnitOfWork unitOfWork = unitOfWorkFactory.Create(cancellationToken))
            {
                await unitOfWork.Begin().NoSync();

                await repositorioDispositivo.Salvar(dispositivo, unitOfWork.Context).NoSync();

                unitOfWork.Commit();
            }

            // The success event is built from the request's nullable value, not from the events
            // the aggregate returned, so a cleared work front is reported with no value.
            return Resultado.Evento(new FrenteTrabalhoDispositivoAlterada(request.Identidade, request.NovaFrenteTrabalho));
        }
    }
}
